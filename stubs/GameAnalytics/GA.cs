// Stand-in for the GameAnalytics Unity SDK (no analytics here): the settings and the design events the game sends; events go nowhere.
public static class GA
{
    public static class SettingsGA
    {
        // false: quitting goes straight to Application.Quit (nothing waits for a submit)
        public static bool DelayQuitToSendData;
    }

    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName, float? eventValue = null)
            {
            }
        }
    }
}

public static class GA_Queue
{
    public static bool QUITONSUBMIT;

    public static void SubmitQueue()
    {
    }

    public static void ForceSubmit()
    {
    }
}
