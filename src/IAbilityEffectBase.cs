// Marks an ability logic class as one that AbilityController asks for its effects (see the IAbilityEffect_* interfaces)
public interface IAbilityEffectBase
{
}
