// Replacement for the KGF framework's base types that KGFSkyBox builds on: a component base,
// the validator interface and the list of messages a validation gives.
using System.Collections.Generic;
using UnityEngine;

public class KGFObject : MonoBehaviour { }

public interface KGFIValidator {
	KGFMessageList Validate ();
}

public class KGFMessageList {
	public readonly List<string> itsErrors = new List<string> ();
	public bool itsHasErrors { get { return itsErrors.Count > 0; } }
	public void AddError (string theMessage) { itsErrors.Add (theMessage); }
}
