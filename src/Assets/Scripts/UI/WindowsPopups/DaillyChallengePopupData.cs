/*
 * Empty init data type for the daily challenge popup.
 */
using UnityEngine;

public class DaillyChallengePopupData  {

	


}
