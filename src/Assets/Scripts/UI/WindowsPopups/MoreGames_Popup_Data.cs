/*
 * Empty init data type for the more games popup.
 */
using UnityEngine;

public class MoreGames_Popup_Data  {

}
