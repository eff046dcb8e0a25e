// Stand-in for the ads service: interstitials are only logged; a rewarded ad is always there and ends at once.
using System;
using UnityEngine;

public class MIBEVO_Show
{
    public static MIBEVO_Show Instance { get; } = new MIBEVO_Show();
    public static bool IncentivizedAvailable => true;
    public static event Action IncentivizedComplited;

    public void ShowNow() => Debug.Log("Ad: interstitial shown");

    public void ShowIncentivized()
    {
        Debug.Log("Ad: rewarded ad shown");
        IncentivizedComplited?.Invoke();
    }
}
