/// <summary>
/// Three login reply states, with Wait first so a default value means waiting.
/// </summary>
public enum LoginRespReturnCode
{
    Wait,
    Success,
    Fail,
}
