using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RhymeTests : Scene
{
	[Fact]
	public void TapCyclesTheSpriteWithItsSoundAndWraps()
	{
		BBS_House1_Script house = Make<BBS_House1_Script>("house", -3);
		house.gameObject.AddComponent<BoxCollider2D>();
		SpriteRenderer renderer = house.gameObject.AddComponent<SpriteRenderer>();
		house.gameObject.AddComponent<AudioSource>().clip = Clip("knock", 5);
		house.windowSprites.AddRange(new[] { Blank("a"), Blank("b"), Blank("c") });
		BBS_gift_Script gift = Make<BBS_gift_Script>("gift", 3);
		gift.gameObject.AddComponent<BoxCollider2D>();
		gift.gameObject.AddComponent<SpriteRenderer>();
		gift.windowSprites.AddRange(new[] { Blank("shut"), Blank("open") });

		Tap(-3);
		Assert.Equal("b", renderer.sprite.name);
		Assert.True(house.GetComponent<AudioSource>().isPlaying);
		Assert.Null(gift.GetComponent<SpriteRenderer>().sprite);
		Tap(-3);
		Tap(-3);
		Assert.Equal("a", renderer.sprite.name);
		Tap(3);
		Assert.Equal("open", gift.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("a", renderer.sprite.name);
		Tap(0);
		Assert.Equal("open", gift.GetComponent<SpriteRenderer>().sprite.name);
	}
}
