/*
 * Startup singleton. Init sets the input mode and frame rate, then initialises the SDK and the
 * data, audio and event singletons. It then copies the saved level, hint and video counts into
 * public fields.
 */
using UnityEngine;
using SDK;
using DG.Tweening.Plugins.Core.PathCore;

/*
 *  Singleton Contain all data and state of current game    
  */
 public class CGameManager : CSingleton<CGameManager>
{
    public int CurLevel;

    public int CurHint;

    public int CurVideo;

    public int LevelToRate;

    public CGameManager()
    {
    }

    public override void Init()
    {
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 30;

        SDKSingleton<SDKManager>.Instance.Init();

        // Data goes first so that the reads below see its first-launch defaults.
        CSingleton<CDataManager>.Instance.Init();
        CSingleton<CAudioManager>.Instance.Init();
        CSingleton<CEventDispatcher>.Instance.Init();

        LevelToRate = 5;

        CurLevel =  CSingleton<CDataManager>.Instance.GetCurLevel();
        CurHint = CSingleton<CDataManager>.Instance.GetCurHint();
        CurVideo = CSingleton<CDataManager>.Instance.GetNumVideo();
    }
}
