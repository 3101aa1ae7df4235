/// <summary>
/// Effect shown when something dies or opens. The value is a FastPool pool id: values above 10000
/// are pooled effects, smaller ones spawn nothing.
/// </summary>
public enum DeathEffect
{
}
