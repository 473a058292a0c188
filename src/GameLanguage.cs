/// <summary>
/// Language codes numbered from 1; no member has the value zero.
/// </summary>
public enum GameLanguage
{
    Vietnamese = 1,
    Thai = 2,
    English = 3,
}
