/*
 * Cross-promotion button: Init sets banner, link and product name, and a click logs the product
 * before opening the link.
 */
using UnityEngine;
using UnityEngine.UI;
using PribeNex;

public class UI_MoreGamesButton : MonoBehaviour
{
    public Image banner;
    private string _url;
    private string productName;

    public void Init(Sprite bannerImage, string url, string gameName)
    {
        Button button = GetComponent<Button>();

        if (button == null)
            Debug.LogError("Mute button - there is no Button");
        else
            button.onClick.AddListener(OnButtoOpen);

        _url = url;
        banner.sprite = bannerImage;
        productName = gameName;
    }

    public void OnButtoOpen() {
        AnalyticsManager.CrossPlatformClick(productName);
        Application.OpenURL(_url);
    }
}
