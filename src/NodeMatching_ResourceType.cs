// The resource a consumed match grid node gives, as handed to the abilities that modify how much of it is gained
public enum NodeMatching_ResourceType
{
    Energy,
    Coolant,
    Ammo,
    Repair,
    Overdrive,
    Scrap,
    XP
}
