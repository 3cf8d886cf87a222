/*
 * Feeds AppValues a URL string and a data string, with resolution tiers, events and packages, then
 * checks what it derives: the game API URL, the event lists, the live packages and the missions
 * the user can see.
 */
using System.Collections.Generic;
using Xunit;

public class AppValuesTests
{
	/// <summary>
	/// API_URL holds two hosts joined by a backquote; the assert below accepts either, so which one
	/// is chosen does not matter.
	/// </summary>
	const string RENLETO = "<API_URL>http://api-a.test`http://api-b.test</API_URL><CDN_URL>http://cdn.test</CDN_URL><FILE_URL>http://file.test</FILE_URL>";
	const string VALUES = "<RES_FILE_RESOLUTION>450,720,1080</RES_FILE_RESOLUTION><RES_FILE_SCALE_BG>1,1,1</RES_FILE_SCALE_BG>"
		+ "<RES_FILE_SCALE_ACTOR>1,1,1</RES_FILE_SCALE_ACTOR><RES_FILE_SCALE_EXTRA>1,1,1</RES_FILE_SCALE_EXTRA>"
		+ "<RES_FILE_SCALE_ILLUST>1,1,1</RES_FILE_SCALE_ILLUST><RES_FILE_SPRITE_CACHE_SIZE>1,1,1</RES_FILE_SPRITE_CACHE_SIZE>"
		+ "<RES_FILE_AUDIO_CACHE_SIZE>1,1,1</RES_FILE_AUDIO_CACHE_SIZE><RES_FILE_PRELOAD_LINE_COUNT>1,1,1</RES_FILE_PRELOAD_LINE_COUNT>"
		+ "<EventItems><eventitem><EventNo>15001</EventNo><Category>Mission</Category><Type>30</Type></eventitem>"
		+ "<eventitem><EventNo>15002</EventNo><Category>Mission</Category><Type>30</Type><Params><need>15001</need></Params></eventitem>"
		+ "<eventitem><EventNo>3001</EventNo><Category>Link</Category><Type>0</Type><RewardGold>50</RewardGold></eventitem></EventItems>"
		+ "<PkgItems><pkgitem><ResNo>7001</ResNo><Category>Pkg</Category><ExpireDt>2001-01-01</ExpireDt></pkgitem>"
		+ "<pkgitem><ResNo>7002</ResNo><Category>Pkg</Category></pkgitem></PkgItems>";

	[Fact]
	public void AppValuesFromTheServerGiveUrlsEventsPackagesAndMissions()
	{
		TestGame.Fresh(false, false);
		AppValues values = DataManager.shared().appData.appValue;
		values.FromRenletoDataString(RENLETO);
		values.FromDataString(VALUES);

		string strUrl = values.strGameApiURL;
		// The URL must begin with one of the two hosts and have no bracketed placeholder left in
		// it.
		Assert.True(strUrl.StartsWith("http://api-a.test/") || strUrl.StartsWith("http://api-b.test/"), strUrl);
		Assert.DoesNotContain("[", strUrl);
		Assert.Equal(3, values.GetEventItems().Count);
		// Only 3001 has the Link category, so the filtered list has one entry.
		Assert.Single(values.GetEventItems("Link"));
		List<AppValues.PackageItem> packages = values.GetPackageItems();
		// Only 7002 is left, because 7001 has an ExpireDt that is already past.
		Assert.Single(packages);
		Assert.Equal(7002, packages[0].nResNo);

		// A mission with a prerequisite stays hidden until the prerequisite is done, then takes its place.
		Assert.Equal(new[] { 15001 }, values.GetMissionItems().ConvertAll(e => e.nEventNo));
		DataManager.shared().appData.user.FromUserDataString("<uev>15001</uev>");
		Assert.Equal(new[] { 15002 }, values.GetMissionItems().ConvertAll(e => e.nEventNo));
	}
}
