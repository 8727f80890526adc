using UnityEngine;

public class RunnerData : ScriptableObject
{
    public float Speed = 20.0f;

    public float FastForwardSpeed = 20.0f;

    public float SwitchLaneSpeed = 15.0f;

    public float FastForwardSwitchLaneSpeed = 15.0f;

    public float SwitchLaneSpeedInAir = 15.0f;

    public float FastForwardSwitchLaneSpeedInAir = 15.0f;

    public float Gravity = 12.0f;

    public float JumpTime = 0.3f;

    public float JumpForce = 20.0f;

    public float FallTime = 0.15f;

    public float SlideMinimumDuration = 0.5f;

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
