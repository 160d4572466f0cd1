/*
 * Coroutine wait that counts down scaled frame time. It stops counting while the shared static
 * isPaused is set, so all such waits freeze and resume together.
 */
using UnityEngine;

public class WaitForGameSeconds : CustomYieldInstruction
{
    public static bool isPaused;

    private float remainingSeconds;

    public WaitForGameSeconds(float seconds)
    {
        remainingSeconds = seconds;
    }

    public override bool keepWaiting
    {
        get
        {
            if (!isPaused)
                remainingSeconds -= Time.deltaTime;
            return remainingSeconds > 0f;
        }
    }
}
