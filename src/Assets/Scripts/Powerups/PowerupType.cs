//Order matters: indexes Powerup.skins
public enum PowerupType
{
    DoubleScore,
    Magnet,
    Jet,
    SpeedBoost,
    StartBoost
}
