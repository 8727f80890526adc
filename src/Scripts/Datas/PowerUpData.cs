public class PowerUpData : BonusData
{
}
