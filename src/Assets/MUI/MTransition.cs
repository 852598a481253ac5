/*
 * Plays an Animator's "Show" or "Hide" state and keeps `isInTransition` true until
 * `OnTransitionDone` is called; `MView` waits on this flag before it moves on to the next
 * transition.
 */
using UnityEngine;

namespace MUI
{
    public class MTransition : MonoBehaviour 
    {
        [HideInInspector]
        public bool isInTransition;

        private Animator _animator;

        public virtual void Awake()
        {
            _animator = GetComponent<Animator>();
        }
        
        public virtual void Show()
        {
            isInTransition = true;
            // Layer 0 at normalized time 0 restarts the state even if it is already playing.
            _animator.Play("Show",0,0);
        }
        
        public virtual void Hide()
        {
            isInTransition = true;
            
            _animator.Play("Hide",0,0);
        }
  
        public void OnTransitionDone()
        {
            isInTransition = false;
        }
    }
}
