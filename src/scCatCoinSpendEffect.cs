using UnityEngine;

using WELRIRIO;
using HDModel;


/// <summary>
/// Shows the signed amount of a resource change. A gain is coloured yellow. A spend enables the
/// particle generator with up to five particles and plays the buy sound. The particle prefab is
/// then chosen from the resource type.
/// </summary>
public class scCatCoinSpendEffect : MonoBehaviour
{
    public scParticleGeneratorNew ParticleGenerator;
    public UILabel lb;

    public void SetAmount(
        Defines.ResourceType rt,
        long amount)
    {
        // For example, 3 gives "+3", -7 gives "-7" and 0 gives "0".
        lb.text = amount.ToString("+#;-#;0");

        if (amount > 0)
        {
            lb.color = Color.yellow;
        }
        if (amount < 0)
        {
            // Particle count equals the amount spent, capped at 5. For example, -3 gives 3 and -12
            // gives 5.
            ParticleGenerator.MySetting.MaxGen =
                (amount > -5 && -amount > 0) ? (int)(-amount) : 5;
            scSoundPlayer.Instance.PlayNear(
                eSOUND.UI_BuySuccess);
        }

        // Enabling the generator starts its coroutine, which waits one frame before spawning, so
        // the prefab list set below is in place in time.
        ParticleGenerator.enabled = amount < 0;

        switch (rt)
        {
            case Defines.ResourceType.CatCoin:
                ParticleGenerator.MySetting.GeneratingPrefabs.Clear();
                ParticleGenerator.MySetting.GeneratingPrefabs.Add(scPrefabs.Instance.Particles.Catcoin_Fade);
                break;
            case Defines.ResourceType.Fish:
                ParticleGenerator.MySetting.GeneratingPrefabs.Clear();
                ParticleGenerator.MySetting.GeneratingPrefabs.Add(scPrefabs.Instance.Particles.Fish_Fade);
                break;
            // Other resource types keep whatever prefab list the generator already had.
            default:
                break;
        }
    }
}
