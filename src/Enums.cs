/// <summary>
/// Ids and values shared by the scripts. Ability ids follow FigureActions.getabilityname.
/// </summary>
public enum Callback
{
    Nothing,
    Ability,
}

public enum Clicktypes
{
    Field,
    Figure,
}

public enum Steps
{
    Move = 0,
    UseAbility = 1,
}

public enum Ability
{
    Clubbing = 1,
    Lightning = 2,
    Strike = 3,
    Explosion = 4,
    Spear = 5, // javelin throw
    Sense = 6,
    Net = 7, // tethering
    Bow = 8,
    Wind = 9,
}

// damage of each ability
public enum AbilityStrength
{
    Clubbing = 20,
    Lightning = 10,
    Strike = 30,
    Explosion = 20,
    Spear = 10,
    Sense = 10,
    SenseBonus = 5, // added per marked figure
    Bow = 15,
    Wind = 15,
}

// energy of an ability in the first slot
public enum AbilityEnergy
{
    Clubbing = 2,
    Lightning = 2,
    Strike = 2,
    Explosion = 2,
    Spear = 2,
    Sense = 2,
    Net = 2,
    Bow = 2,
    Wind = 2,
}

// energy of an ability in the second slot
public enum AbilityEnergyList
{
    CLubbing = 5,
    Lightning = 5,
    Strike = 5,
    Explosion = 5,
    Spear = 5,
    Sense = 5,
    Net = 5,
    Bow = 5,
    Wind = 5,
}
