using UnityEngine;
using UnityEngine.UI;

public class ViewSubCategory : MonoBehaviour 
{
	// inspector -------------------------------------------------------------------
	public string 	id;
	public GameObject 	content;

	// code ------------------------------------------------------------------------
	Button _button;

	// API -------------------------------------------------------------------------
	public void Show()
	{
		if(_button == null)
		{
			_button = GetComponent<Button>();
		}

		_button.interactable = false;
		_button.GetComponent<Animator>().Play("Disabled", 0, 0);
		content.SetActive(true);
	}

	public void Hide()
	{
		if(_button == null)
		{
			_button = GetComponent<Button>();
		}
		
		_button.interactable = true;
		content.SetActive(false);
	}
}
