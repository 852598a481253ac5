using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

public class FBProxy : MSingleton<FBProxy>
{
    private System.Action<bool> _onFbLoginDone;

    public override void Awake(){
        DontDestroyOnLoad(this);
        base.Awake();
    }

    public static bool IsFbInitialized()
    {
        return FB.IsInitialized;
    }

    public static bool IsFbLoginedIn()
    {
        return FB.IsLoggedIn;
    }
    
    public void InitializeFbAnalytics()
    {
        FB.ActivateApp();
    }

    public void SetUserToken()
    {
        GameData.facebookToken = AccessToken.CurrentAccessToken.TokenString;
    }

    public void InitFacebook(System.Action callback)
    {
        FB.Init(callback.Invoke);
    }

    public void LoginToFacebook(System.Action<bool> onDone)
    {
        _onFbLoginDone = onDone;

        var perms = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, LoginToFacebookCallback);
    }

    void LoginToFacebookCallback(IResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError(result.Error);
            _onFbLoginDone(false);
        }
        else
        {
            FB.API("/me/?fields=id,first_name", HttpMethod.GET, GetUsername);
        }
    }

    void GetUsername(IResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            _onFbLoginDone(false);
            return;
        }
        SetUserToken();
        

        Dictionary<string, object> profile = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        GameData.facebookUserName = profile["first_name"].ToString();
        _onFbLoginDone(true);
    }

    public void OpenInviteDialog()
    {
        FB.Mobile.AppInvite(new System.Uri("https://fb.me/YOUR_APP_LINK_ID"), null);
    }

    public void GetUserProfilePicture(string fbID, System.Action<string, Texture2D> callback)
    {
        FB.API("https://graph.facebook.com/" + fbID + "/picture?height=128", HttpMethod.GET, result => {
            if (!string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
            {
                callback(fbID, GameData.Instance.defaultProfileAvatar);
                return;
            }

            if (result.Texture != null)
            {
                callback(fbID, result.Texture);
            }
            else
            {
                callback(fbID, GameData.Instance.defaultProfileAvatar);
            }
        });
    }

    public void OpenFbSharePopup()
    {
        AnalyticsManager.OnPlayerSharedGameOnFacebook();
        string link = string.Empty;
        #if UNITY_IOS
        link = "http://itunes.apple.com/app/idYOUR_APP_ID";
        #elif UNITY_ANDROID
        link = "https://play.google.com/store/apps/details?id=com.CallaFen.BuddyDash";
        #endif

        FB.ShareLink(new System.Uri(link), string.Empty, string.Empty);
    }

    public void Logout()
    {
        FB.LogOut();
    }
}
