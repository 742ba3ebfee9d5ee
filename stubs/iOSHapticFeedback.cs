// Stand-in for the iOS haptic feedback plug-in (iOSHapticFeedback): no device; each pulse is one line
// on standard output.
using System;

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { Success, Failure }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    public void Trigger(iOSFeedbackType feedbackType) => Console.WriteLine("Haptic: " + feedbackType);
}
