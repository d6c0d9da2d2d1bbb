/*
 * Registers itself with UpdateManager in Awake, so overrides must call base.Awake().
 */
using UnityEngine;

public class OverridableMonoBehaviour: MonoBehaviour {
    protected virtual void Awake() {
        UpdateManager.AddItem(this);
    }

    public virtual void UpdateMe() { }
}
