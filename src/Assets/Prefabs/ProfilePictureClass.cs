/*
 * Serializable holder that pairs an fbID string with its Texture2D picture, with both set by the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class ProfilePictureData
{
	public string fbID;
	public Texture2D picture;

	public ProfilePictureData(string fbID, Texture2D picture)
	{
		this.fbID = fbID;
		this.picture = picture;
	}

}
