/*
 * The progress that is saved: the highest level unlocked.
 */
[System.Serializable]
public class DataSave {
	public SafeInt levelMax = new SafeInt(1);
}
