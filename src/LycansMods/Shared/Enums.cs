/*
 * Shared numeric enumerations with explicit values, so the same integers mean the same thing in
 * every mod.
 */
namespace LycansMods.Shared
{
    public enum CanMoveDecision
    {
        NoOpinion = 0,
        Allow = 1,
        Deny = 2,
    }

    public enum ExtendedRole
    {
        Villager = 0,
        Alchemist = 1,
        Hunter = 2,
        Wolf = 3,
        Porcupines = 4,
        Knight = 5,
        Alpha = 6,
        Snake = 7,
        LittleGirl = 8,
        Rat = 9,
        None = 10,
        Maire = 11,
        BigWolf = 12,
        Chef = 13,
    }

    /// <summary>
    /// Before or After, the phase passed to HookPipeline.Register.
    /// </summary>
    public enum HookPhase
    {
        Before = 0,
        After = 1,
    }

    public enum ModConfigFieldType
    {
        Bool = 0,
        Int = 1,
        Float = 2,
        Choice = 3,
    }

    public enum ProposalStatus
    {
        Empty = 0,
        PendingHost = 1,
        Voting = 2,
        Accepted = 3,
        Rejected = 4,
    }
}
