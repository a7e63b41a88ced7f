// NotCompleted sits below EASY, so a mission's top difficulty compares lower until it is done.
public enum Difficulty
{
    NotCompleted = -1,
    EASY = 0,
    MEDIUM = 1,
    HARD = 2
}
