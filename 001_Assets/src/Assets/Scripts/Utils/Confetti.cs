/*
 * Starts a particle burst once per component. After the delay, it gives three light haptic pulses
 * 0.6 s apart, each followed 0.1 s later by a move of the object.
 */
using System.Collections;
using Alpha;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class Confetti : MonoBehaviour
{
    private ParticleSystem _system;
    private bool _started;

    public void Explode(float delay = 0)
    {
        // _started is never cleared, so later calls do nothing.
        if (_started)
        {
            return;
        }
        
        _system = gameObject.GetComponent<ParticleSystem>();
        if (_system == null)
        {
            return;
        }

        var main = _system.main;
        // The same delay is set as the particles' start delay and awaited by the coroutine.
        main.startDelay = delay;
        _started = true;
        StartCoroutine(ExplodeInner(delay));
    }

    private IEnumerator ExplodeInner(float delay)
    {
        yield return new WaitForSeconds(delay);
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
        yield return new WaitForSeconds(0.1F);
        // The three moves sum to zero in x (-150 + 300 - 150) and y (-90 + 20 + 70), so the object
        // ends where it began.
        transform.Translate(-150, -90, 0);
        yield return new WaitForSeconds(0.5F);
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
        yield return new WaitForSeconds(0.1F);
        transform.Translate(300, 20, 0);
        yield return new WaitForSeconds(0.5F);
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
        yield return new WaitForSeconds(0.1F);
        transform.Translate(-150, 70, 0);
    }
}
