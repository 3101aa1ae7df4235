/// <summary>
/// A plain data holder for a character's level, nickname, race and pet.
/// </summary>
public class Character 
{
	public int level;
	public string nickname;
	public int race;
	public int pet;
}
