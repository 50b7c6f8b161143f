/// <summary>
/// Names the eight compass directions in clockwise order, starting from north.
/// </summary>
public enum ECompassDirection
{
    north,
    northeast,
    east,
    southeast,
    south,
    southwest,
    west,
    northwest
}
