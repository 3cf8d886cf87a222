using System.Collections.Generic;

/// <summary>
/// Scene scripts from the StorydataItem rows that the resource data holds.
/// </summary>
public static class StoryManager
{
	/// <summary>
	/// The lines of one scene of one hero, keyed by line number 1..N; Get returns null past the end.
	/// </summary>
	public static HDecTree LoadStory(int a_nSceneNo, int a_nHeroNo) {
		HDecTree tree = new HDecTree();
		List<string> ltRows = ResManager.shared().GetResRows("StorydataItem");
		for(int i = 0; i < ltRows.Count; i++) {
			StorydataItem item = new StorydataItem();
			item.FromDataString(ltRows[i]);
			if(item.nHeroNo == a_nHeroNo && item.nScene == a_nSceneNo)
				tree.Set(item, item.nLineNum);
		}
		return tree;
	}
}
