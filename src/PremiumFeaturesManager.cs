/*
 * Exposes one Inspector switch through a static Instance set in Awake.
 */
using UnityEngine;

public class PremiumFeaturesManager : MonoBehaviour
{
    public static PremiumFeaturesManager Instance;
    public bool enablePremiumFeatures;

    void Awake()
    {
        Instance = this;
    }
}
