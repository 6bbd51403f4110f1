// Stands in for the link to an off-screen effect camera (nothing is rendered).
using UnityEngine;

public class scOutCameraLinker : MonoBehaviour
{
}
