/// <summary>
/// Two public mutable integer fields, Start and End.
/// </summary>
internal struct IntRange {
  public int Start;
  public int End;
}
