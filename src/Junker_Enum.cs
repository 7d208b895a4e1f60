/// <summary>
/// Lists the junker kinds, with None as the final value.
/// </summary>
public enum Junker_Enum { Stack1, Stack2, Stack3, Stack4, StackVan, ConcreteMixer, None }
