using UnityEngine;

using HDModel;

/// <summary>
/// Start and Update are empty, so the component has no behaviour of its own.
/// </summary>
public class scFieldPositionerForCat : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
