/// <summary>
/// The button of a prompt box that was pressed, handed to the owner's PromptBoxResponse.
/// </summary>
public enum PROMPTBOXTAG
{
    CLOSE,
    DETERMINE,
    CANCLE,
    MIDDLE,
}

/// <summary>
/// Prompt box layouts: which of OK, Cancel, the middle button and the corner close button show.
/// </summary>
public enum PROMPTBOXTYPE
{
    ONLY_DETERMINE,                         //OK
    ONLY_CLOSE,                             //OK and close
    DETERMINE_AND_CANCLE,                   //OK, Cancel and close
    DETERMINE_AND_CANCLE_AND_MIDDLE,        //OK, Cancel, middle and close
    DETERMINE_AND_CANCLE_WITHOUT_CLOSE,     //OK and Cancel
}
