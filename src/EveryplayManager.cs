using Core.Utils;

/// <summary>
/// Established in order to explain that there is no use of the system.. in an application, but ensure that functionality is 
/// still present and does not break builds/tests
/// </summary>
public class EveryplayManager: MonoSingleton<EveryplayManager>
{
    protected override void Init()
    {
    }

    /// <summary>
    /// Always false, so callers always see recording as not started. StopRecording behaves the same
    /// way.
    /// </summary>
    public bool StartRecording()
    {
        return false;
    }

    public bool StopRecording()
    {
        return false;
    }

    public void ShowRecording()
    {
    }

   
    /// <summary>
    /// Analytics still go out although no recording is ever made.
    /// </summary>
    public void SendReplayPressedAnalyticEvent(string method)
    {
      
        Core.Analytics.Dispatcher.SendEvent("replay_moment_clicked", "method", method);
        
    }

    public void SendUploadAnalyticEvent(string method, int videoID)
    {
      
        // video_id is sent as an int and method as a string.
        Core.Analytics.Dispatcher.SendEvent("replay_moment_shared",
            new Core.Analytics.Dispatcher.Param { name = "method", value = method },
            new Core.Analytics.Dispatcher.Param { name = "video_id", value = videoID }
            );
        
    }
}
