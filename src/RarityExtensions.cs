/// <summary>
/// Maps each rarity to a weight that gets smaller as rarity rises: Common 4, Rare 3, Epic 2,
/// Legendary 1. Any other value gives -1.
/// </summary>
public static class RarityExtensions
{

    public static int getWeighting(this Rarity rarity)
    {
        int weighting = -1;

        switch (rarity)
        {
            case Rarity.Common:
                weighting = 4;
                break;
            case Rarity.Rare:
                weighting = 3;
                break;
            case Rarity.Epic:
                weighting = 2;
                break;
            case Rarity.Legendary:
                weighting = 1;
                break;
            default:
                break;
        }

        return weighting;
    }
}
