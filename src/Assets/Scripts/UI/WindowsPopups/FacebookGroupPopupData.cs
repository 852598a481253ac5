/*
 * Empty init data type for the Facebook group popup.
 */
using UnityEngine;

public class FacebookGroupPopupData {

}
