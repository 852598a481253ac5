/*
 * Switches between panels keyed by `T`, one at a time. Awake collects the referenced views and
 * hides them all instantly. `SwitchPanel` runs a coroutine that hides the current view and waits
 * until its `isInTransition` clears, then shows the new view and waits again. Views report the end
 * of a transition only through that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MUI
{
	public abstract class MController<T> : MBaseController
	{
        public T defaultPanel;
  
        public MBaseView[] ViewReferences;

		private MBaseView _currentView;
        
        public List<MView<T>> panels = new List<MView<T>>();

        public override MBaseView CurrentView
        {
            get { return _currentView; }
            set { _currentView = value; }
        }

        public virtual void Awake()
        {
	        foreach (var view in ViewReferences)
	        {
		        // Only entries that are `MView<T>` of this same `T` can later be found by
		        // `GetPanel`.
		        panels.Add(view as MView<T>);
		        view.HideImmediately();
	        }
	        _currentView = null;
        }

        public virtual void SwitchPanel(T panelToOpen)
        {
	        var newPanel = GetPanel(panelToOpen); 
	        // Requesting the panel that is already current does nothing.
	        if (_currentView == newPanel) return;
	        
	        // Starting the coroutine by name allows it to be stopped by the same name.
	        StartCoroutine("SwitchPanelOverTime",newPanel);
        }

        IEnumerator SwitchPanelOverTime(MBaseView newView)
        {
	        if (_currentView != null)
	        {
		        _currentView.Hide();
		        // Polls once per frame until the view clears the flag, which `MView` does in
		        // `OnHided`.
		        while (_currentView.isInTransition)
			        yield return null;
		        _currentView = null;
	        }
	        _currentView = newView;
	        _currentView.Show();
	        while (_currentView.isInTransition)
		        yield return null;
        }
        
        private MView<T> GetPanel(T panelType)
		{
            // Returns null when no panel has this type; `SingleOrDefault` throws if two panels
            // share it.
            return panels.SingleOrDefault(o => EqualityComparer<T>.Default.Equals(o.Type, panelType));
		}
        
		public override MBaseView HideCurrentPanel()
		{
			if (_currentView != null)
			{
                _currentView.Hide();
                return _currentView;
            }
			return null;
		}

		public override MBaseView ShowDefaultPanel()
		{
            SwitchPanel(defaultPanel);
            // Returns the target panel right away, before its transition has finished.
            return GetPanel(defaultPanel);
		}
    }
}
