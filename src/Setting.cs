// Level themes; Mountains puts a transition tile between chunks.
public enum Setting
{
    Meadows,
    Mountains
}
