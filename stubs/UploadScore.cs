// Stand-in for the client of the game's score server, which is not available here
// (GlobalSetting.bIsUploadScore is false in this build): the start of a game sends nothing.
using System.Collections;

public class UploadScore
{
    public static IEnumerator GameStart()
    {
        yield break;
    }
}
