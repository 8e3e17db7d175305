/*
 * Checks sound and particle effects by driving the game and then reading SoundController's private
 * speaker fields through the Field helper. One test sets the Options volumes and follows a
 * purchase sound from the playing list back into the pool of free speakers. The other sends a
 * silver coin packet to a bought desktop, then waits for its particle object to appear and be
 * destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    [Fact]
    public void PurchaseSoundReturnsToPoolAndVolumesApply()
    {
        StartLevel();
        SoundController sound = SoundController.instance;
        Click("Menu");
        Click("Options");
        Assert.True(HostInput.Slide("Music", 0.5f));
        Assert.True(HostInput.Slide("Effects", 0.5f));
        // Music plays at a fifth of its setting.
        Assert.Equal(0.1f, Field<AudioSource>(sound, "musicSpeaker").volume, 3);
        Click("Back");
        Click("Resume");

        Buy("Computers", "Desktop Computer");
        List<AudioSource> playing = Field<List<AudioSource>>(sound, "playingSpeakers");
        AudioSource purchase = playing.Single(s => s.clip.name == "cashRegister");
        Assert.True(purchase.isPlaying);
        // The purchase clip plays at 0.3 of the effects setting: 0.3 × 0.5 = 0.15, compared to 3
        // decimal places.
        Assert.Equal(0.3f * 0.5f, purchase.volume, 3);
        Wait(purchase.clip.length + 1);
        Assert.DoesNotContain(purchase, playing);
        Assert.Contains(purchase, Field<Queue<AudioSource>>(sound, "availableSpeakers"));
    }

    [Fact]
    public void CoinReachingComputerPlaysParticlesThenTheyGo()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Click("Ready");
        // Silver: the basic desktop's own coins are all bronze.
        SendPacket(PacketType.CURRENCY_SILVER);
        GameObject particles = null;
        for (int i = 0; i < 200 && particles == null; i++)
        {
            Wait(0.1f);
            particles = EngineHost.RootObjects.FirstOrDefault(go => go.name == "SilverCoins(Clone)");
        }
        Assert.NotNull(particles);
        Assert.True(particles.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(new Vector3(3, 4, 0), particles.transform.position);
        Wait(particles.GetComponent<ParticleSystem>().duration + 0.2f);
        // == null is true once the object is destroyed, because engine Object equality treats
        // destroyed objects as null even though the reference is still held.
        Assert.True(particles == null, "the coin particles were not cleaned up");
    }

    static T Field<T>(object owner, string name)
    {
        // GetField returns null for a name that doesn't match a private instance field, so a
        // misspelt name ends in a NullReferenceException.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
