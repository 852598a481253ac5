/*
 * Empty init data type for the daily bonus popup.
 */
using UnityEngine;

public class DailyBonusPopupData  {

}
