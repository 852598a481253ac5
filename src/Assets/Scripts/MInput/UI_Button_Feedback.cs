/*
 * Adds click feedback to the Button on the same GameObject: Start subscribes OnClick, which plays
 * haptics only where HapticManager reports support and then, independently of that check, plays a
 * sound through the SoundManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PribeNex
{
    public class UI_Button_Feedback : MonoBehaviour 
    {
        public bool hapticImpact = true;
        public ImpactFeedback hapticImpactType;

        public bool hapticSelection = false;

        public bool clickSfxEnabled;
        public Sfx_Single onClickSfx;

    	// Use this for initialization
    	void Start () {
            Button button = GetComponent<Button>();

            if (button == null)
                Debug.LogError("UI_Button_Feedback - there is no Button");        
            else
                button.onClick.AddListener(OnClick);
    	}

        void OnClick()
        {
            if (HapticManager.IsSupported())
            {
                if (hapticImpact)
                    HapticManager.Impact(hapticImpactType);

                // Impact and selection are separate flags, so with both set a single click fires
                // both haptic calls.
                if (hapticSelection)
                    HapticManager.Selection();
            }

            if (clickSfxEnabled)
            {
                SoundManager.Instance.PlaySingleSfx(onClickSfx);
            }
        }
    }
}
