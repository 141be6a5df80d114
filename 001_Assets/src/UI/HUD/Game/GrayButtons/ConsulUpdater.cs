/*
 * Keeps a counter text showing the consuls left. Load stores the text and subscribes to
 * ConsulChangedEvent, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class ConsulUpdater : MonoBehaviour
{
    private KText _counter;

    public void Load(KText counter)
    {
        _counter = counter;
        Events.Instance.AddListener<ConsulChangedEvent>(OnConsulChanged);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<ConsulChangedEvent>(OnConsulChanged);
    }

    private void OnConsulChanged(ConsulChangedEvent e)
    {
        _counter.Text = e.Left.ToString();
    }
}
