using UnityEngine;

// A panel that effects are placed on.
public interface IEffectPanel
{
	Transform GetTransform();
}
