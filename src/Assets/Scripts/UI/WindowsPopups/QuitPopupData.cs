/*
 * Empty init data type for the quit popup.
 */
using UnityEngine;

public class QuitPopupData {

}
