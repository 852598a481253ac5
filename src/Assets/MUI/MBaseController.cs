/*
 * Non-generic base, so code can hold any panel controller and work with its current view without
 * knowing the panel key type.
 */
using UnityEngine;

namespace MUI
{
	public abstract class MBaseController : MonoBehaviour
	{
		public bool showDefaultPanel;
  
		public abstract MBaseView CurrentView { get; set; }
  
		public abstract MBaseView ShowDefaultPanel();

		public abstract MBaseView HideCurrentPanel();
	}
}
