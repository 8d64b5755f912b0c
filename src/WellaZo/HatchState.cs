/*
 * Recruit stages; the tests expect Idle, then Hatching, then Completed, and Idle again.
 */
namespace WellaZo
{
    public enum HatchState
    {
        Idle,
        Hatching,
        Completed
    }
}
