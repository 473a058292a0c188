/// <summary>
/// Player quality; the values are the quality numbers of the tables (1 and up).
/// </summary>
public enum EPLAYERQUALITY
{
    eplayerquality_polar = 5,
}
