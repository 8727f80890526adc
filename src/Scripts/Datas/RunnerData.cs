using UnityEngine;

public class RunnerData : ScriptableObject
{
    public double Speed = 20.0;

    public double FastForwardSpeed = 20.0;

    public double SwitchLaneSpeed = 15.0;

    public double FastForwardSwitchLaneSpeed = 15.0;

    public double SwitchLaneSpeedInAir = 15.0;

    public double FastForwardSwitchLaneSpeedInAir = 15.0;

    public double Gravity = 12.0;

    public double JumpTime = 0.30000001192092896;

    public double JumpForce = 20.0;

    public double FallTime = 0.15000000596046448;

    public double SlideMinimumDuration = 0.5;

    public int InitialRetryPrice = 5;

    public int InitialCompletePrice = 25;

    public int nbGoldWhenPerfect = 5;

    public int adsDisplayedEvery = 3;

    public AnimationCurve JumpCurves = AnimationCurve.EaseInOut(0f, 1f, 1f, 0.3f);

    public AnimationCurve FallCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0.3f);

    public float SectionSpecialSpeed_CordsLadder = 10f;

    public float SectionSpecialDuration_CordsLadder = 1f;

    public float SectionSpecialSpeed_Tyrolienne = 10f;
    
    public float SectionSpecialDuration_Tyrolienne = 1f;

    public float SectionSpecialSpeed_SmashingPillars = 10f;
    
    public float SectionSpecialDuration_SmashingPillars = 1f;

    public float SectionSpecialSpeed_Halloween = 10f;
    
    public float SectionSpecialDuration_Halloween = 1f;

    public float SectionSpecialSpeed_Rouleau = 10f;
    
    public float SectionSpecialDuration_Rouleau = 1f;

    public float SectionSpecialSpeed_Balancoire = 10f;
    
    public float SectionSpecialDuration_Balancoire = 1f;

    public int RemoveMoney_WhenAnimal_Qty = -5;

    [Space(20f)]
    public string version = string.Empty;
}
