/*
 * Keeps shared static state so TryAdvanceCounter succeeds at most twenty times until Reset, and
 * only for a new, even rounded value.
 */
using BrineRa;

internal class LapTracker
{
    private static int remainingCount = 20;
    private static int lastValue = -1;

    public static void Reset()
    {
        remainingCount = 20;
        lastValue = -1;
    }

    public static bool TryAdvanceCounter(bool enabled, double value)
    {
        if (!enabled || remainingCount == 0)
            return false;

        int rounded = ConversionUtils.Round(value, true);
        if (rounded == lastValue)
            return false;

        // Stored before the parity check, so an odd value still blocks its own repeat.
        lastValue = rounded;
        if (rounded % 2 != 0)
            return false;

        remainingCount--;
        return true;
    }
}
