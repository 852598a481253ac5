/*
 * A serializable pair of an avatar ID and its score.
 */
using System;

[Serializable]
public class SocialGoal
{
    public string avatarID;
    public long score;

    public SocialGoal(string avatarID, long score)
    {
        this.avatarID = avatarID;
        this.score = score;
    }

}
