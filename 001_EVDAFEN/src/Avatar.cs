/// <summary>
/// A product that can be chosen as the player's avatar. Owned is true for the default avatar
/// without any purchase; for any other avatar it asks the avatar manager whether its ID was bought.
/// </summary>
public class Avatar : Product
{
    public bool DefaultAvatar = false;

    public const int NormalSpriteID = 24;
    public const int ExpertSpriteID = 30;
    public const int MatrixSpriteID = 29;

    public const int EnergyRedSpriteID = 26;
    public const int EnergyBlueSpriteID = 27;
    public const int EnergyGreenSpriteID = 28;

    public bool Owned
    {
        get
        {
            if(DefaultAvatar)
            {
                return true;
            }

            return AvatarManager.Have(ID);
        }
    }
}
