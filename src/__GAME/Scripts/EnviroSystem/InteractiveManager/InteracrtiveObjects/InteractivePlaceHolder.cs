using UnityEngine;

//Marks where a block's item goes: the kind of item to place there
public class InteractivePlaceHolder : MonoBehaviour
{
    public CollectableItemType type;
}
