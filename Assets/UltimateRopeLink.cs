/*
 * Component that holds only one public boolean, ExtensibleKinematic, set per object.
 */
using UnityEngine;

public class UltimateRopeLink : MonoBehaviour {

    public bool ExtensibleKinematic;

}
