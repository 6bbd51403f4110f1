// Stands in for the Epic Toon FX player drawn by an off-screen camera in front of the UI: plays nothing (its prefab's scHaveLifetime removes it).
using UnityEngine;

public class scFxFromEpicToonOutCam_Normal_FrontOfUI : MonoBehaviour
{
	public void InitOnlyFirstTime(GameObject fx)
	{
	}
}
