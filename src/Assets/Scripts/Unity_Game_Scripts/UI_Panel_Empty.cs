/*
 * Blank panel that only hides every top-bar element before the base Show runs.
 */
using UnityEngine;
using MUI;

public class UI_Panel_Empty : MView<UIGamePlayPanel> {
	public override UIGamePlayPanel Type{
		get
		{
			return UIGamePlayPanel.Empty;
		}
	}

	public override void Show()
	{
		UiTopBar.Instance.SetVisible(false,false,false,false,false);
		base.Show();
	}
}
