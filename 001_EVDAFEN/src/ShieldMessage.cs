/*
 * A pooled entity that shows localized text and returns itself to the object pool three seconds
 * after Play.
 */
using UnityEngine;
using EVDAFEN;

public class ShieldMessage : Entity
{
    [SerializeField] private DynamicFont _text;

    public void Play()
    {
        // Invoke finds the method by its name string, so renaming Recycle breaks the timer.
        Invoke("Recycle", 3f);
    }

    public void SetStringID(string stringID)
    {
        _text.Text = stringID.Localize();
    }

    private void Recycle()
    {
		ObjectPool.instance.PoolObject<ShieldMessage>(this);
    }
}
