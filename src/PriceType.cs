/// <summary>
/// Currency of a price, used by quest rewards and TopStatUI's flying-goods mark.
/// </summary>
public enum PriceType
{
    Gold,
    Dia
}
