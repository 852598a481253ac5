/*
 * Contract for panels: an animated show and hide with completion hooks, an instant hide, and an
 * `isInTransition` flag that controllers poll.
 */
using UnityEngine;

namespace MUI
{
	public abstract class MBaseView : MonoBehaviour
	{
        [HideInInspector]
        public bool isInTransition;
        
		public abstract void Show();

		public abstract void OnShowed();

		public abstract void Hide();

		public abstract void OnHided();

		public abstract void HideImmediately();
	}
}
