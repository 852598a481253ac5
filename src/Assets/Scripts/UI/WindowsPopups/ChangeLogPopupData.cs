/*
 * Carries the changelog entry list handed to ChangeLogPopup's Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeLogPopupData  {

	public List<ChangeLogData> data = new List<ChangeLogData>();

	public ChangeLogPopupData(List<ChangeLogData> data) {
		this.data = data;
	}
}
