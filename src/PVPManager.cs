/*
 * A single instance, created on first call, that keeps the battle text as a list of non-blank
 * lines. Each call to LoadWarFile decodes a UTF-8 byte buffer and replaces the whole list.
 */
using System.Collections.Generic;
using System.Text;

public class PVPManager
{
    //篮板扣篮特效
    public bool isPlayDunkBackBoardEffect = false;

    //战斗文本，一行一条
    public List<string> warTextLines = new List<string>();

    private static PVPManager _instance = null;
    public static PVPManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PVPManager();
        }
        return _instance;
    }

    /// <summary>
    /// Keeps the battle text's lines (UTF-8) for the match.
    /// </summary>
    public void LoadWarFile(byte[] data)
    {
        warTextLines.Clear();
        foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
        {
            // Whitespace-only lines are dropped, and TrimEnd removes the carriage return left by
            // splitting CRLF text on '\n'. For example, "a\r\n\r\nb" gives ["a", "b"].
            if (line.Trim().Length > 0)
            {
                warTextLines.Add(line.TrimEnd('\r'));
            }
        }
    }
}
