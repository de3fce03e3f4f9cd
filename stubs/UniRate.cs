// Stand-in for the UniRate rate-us dialog (not its code): it shows the message and waits for the
// person's answer, which the host passes on, then fires the matching event.
using System;

public class UniRate
{
    public enum Error { NetworkNotAvailable }

    static UniRate s_Instance;
    public static UniRate Instance { get { return s_Instance ?? (s_Instance = new UniRate()); } }

    public string message = string.Empty;
    public bool isPrompting { get; private set; }
    public event Action OnUserAttemptToRate;
    public event Action OnUserDeclinedToRate;
    public event Action OnUserWantReminderToRate;
#pragma warning disable 67 // the game listens for it; this stand-in never fails
    public event Action<Error> OnUniRateFaild;
#pragma warning restore 67

    public void PromptIfNetworkAvailable()
    {
        Console.WriteLine("Rate dialog: " + message + " [rate / remind / decline]");
        isPrompting = true;
    }

    /// <summary>The person's answer: "rate", "remind" or "decline".</summary>
    public void Answer(string answer)
    {
        if (!isPrompting) return;
        isPrompting = false;
        Action handler = answer == "rate" ? OnUserAttemptToRate : answer == "remind" ? OnUserWantReminderToRate : OnUserDeclinedToRate;
        if (handler != null) handler();
    }

    internal static void Reset() { s_Instance = null; }
}
