
// One level of a level bank file, as PackGeneratorFile.init cuts it out.
public class PackGeneratorLevel {

	public float diff;
	public char start;
	public char finish;
	// The bank file's name with "-" and the level's index in it.
	public string location;
	// The level's text, ending with the level separator as in the file.
	public string datas;
}
