/*
 * Panel type whose only behaviour comes from UIBhvr; Update is empty.
 */
using UnityEngine;

public class UIPrompt : UIBhvr
{
	void Update ()
    {
	}
}
