/// <summary>
/// An empty serializable class that holds no data and no behaviour.
/// </summary>
[System.Serializable]
public class SfxCoinSequence
{
}
