using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ViewSubCategoryController : MonoBehaviour 
{
	// inspector -------------------------------------------------------------------
	public string 	defaultSubcategory;
	public List<ViewSubCategory> subcategories = new List<ViewSubCategory>();
	
	// code ------------------------------------------------------------------------
	ViewSubCategory currentSubcategory;

	// API -------------------------------------------------------------------------
	public void Activate()
	{
		if(string.IsNullOrEmpty(this.defaultSubcategory) == false)
		{
			this.ShowSubcategory(this.defaultSubcategory);
		}
	}

	public void ShowSubcategory(string id)
	{
		ViewSubCategory newSubcategory = this.subcategories.SingleOrDefault(o => o.id == id);

		if(this.currentSubcategory != null)
		{
			if(this.currentSubcategory.id == newSubcategory.id) 
			{
				return;
			}

			this.currentSubcategory.Hide();
		}
		
		this.currentSubcategory = newSubcategory;
		newSubcategory.Show();
	}

	public void HideAllSubcategories()
	{
		foreach(ViewSubCategory subcategory in this.subcategories)
		{
			subcategory.Hide();
		}

		this.currentSubcategory = null;
	}
}
