// Stand-in for UnityEngine's SystemLanguage (the Unity engine is not here): the languages the game names, with Unity's values.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Spanish = 34,
    }
}
