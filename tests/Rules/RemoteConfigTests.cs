using UnityEngine;
using Xunit;

namespace Tests
{
	public class RemoteConfigTests : Engine
	{
		/// <summary>
		/// The cached response is mapped when the config wakes; the responses are the ones the class knows, used as
		/// they are.
		/// </summary>
		[Theory]
		[InlineData("4439f14af03c1454a886a3b24101197e", -1)]
		[InlineData("dcfcd07e645d245babe887e5e2daa016", 0)]
		[InlineData("28c8edde3d61a0411511d3b1866f0636", 1)]
		[InlineData("665f644e43731ff9db3d341da5c827e1", 2)]
		[InlineData("1a1f289428bd7ab3beb8a89d4c90b22f", 3)]
		[InlineData("eb4fe264c10eb7a528b047aa983a4829", 4)]
		[InlineData("38026ed22fc1a91d92b5d2ef93540f20", 5)]
		[InlineData("", 5)]
		[InlineData(null, 0)]
		public void CachedResponseMapsToItsAdsProfile(string cached, int id)
		{
			if (cached != null)
			{
				PlayerPrefs.SetString("arc", cached);
			}
			Assert.Equal(id, new GameObject("config").AddComponent<RemoteConfig>().AdsConfigId);
		}
	}
}
