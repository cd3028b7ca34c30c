namespace Priderel.Presentation.Enums
{
    /// <summary>
    /// How hard a challenge looks: easy at 70% or better, medium from 40%, hard below.
    /// </summary>
    public enum ChallengeGroup
    {
        easy,
        medium,
        hard
    }
}
