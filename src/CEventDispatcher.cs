/*
 * Normal event dispatcher is simple event programming pattern.
 * Dispatcher  can be call the event 
 * Listener will listen to receive from dispacher , filter and respond   
 */
public class CEventDispatcher : CSingleton<CEventDispatcher>
{
    public CEventDispatcher() { }

    public delegate void TriggerHelp();
    /// <summary>
    /// The events are static, so subscribing needs no instance. A subscriber that does not
    /// unsubscribe stays referenced.
    /// </summary>
    public static event TriggerHelp OnTriggerHelp;

    public delegate void SuccessDone(string idDone);
    public static event SuccessDone OnSuccessDone;

    public override void Init()
    {
        
    }

    //--------DISPATCH EVENTS ------------ BEGIN
    public void BroadcastTriggerHelp()
    {
        // Invoking an event with no subscribers would throw, so it is checked for null first.
        if (OnTriggerHelp != null)
            OnTriggerHelp();
    }

    public void BroadcastSuccessDone(string idDone)
    {
        if (OnSuccessDone != null)
            OnSuccessDone(idDone);
    }
}
