/// <summary>
/// Declares the three move directions and four hit-quality grades.
/// </summary>
public enum directon { right, left, forward }
public enum ComboState { Excellent, Great, Save, Missing }
