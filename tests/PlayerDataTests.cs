/*
 * Exercises PlayerData alone, with no host or scene. A never recorded animal and index read NONE,
 * and a later update for the same pair replaces the earlier one. Deleting by type removes only
 * that animal's entries.
 */
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    [Fact]
    public void HiddenObjectStatesUpdateInPlaceDeleteByTypeAndReadNoneWhenNeverRecorded()
    {
        var fox = Resources.Load<HiddenObjectType>("Fox");
        var owl = Resources.Load<HiddenObjectType>("Owl");
        var data = new PlayerData();
        Assert.Equal(HiddenObjectState.NONE, data.GetHiddenObjectFoundState(fox, 0));

        data.HiddenObjectsFoundUpdate(0, fox, HiddenObjectState.DEACTIVATED);
        data.HiddenObjectsFoundUpdate(0, fox, HiddenObjectState.FOUND);
        data.HiddenObjectsFoundUpdate(1, fox, HiddenObjectState.ACTIVATED);
        data.HiddenObjectsFoundUpdate(0, owl, HiddenObjectState.ACTIVATED);
        Assert.Equal(HiddenObjectState.FOUND, data.GetHiddenObjectFoundState(fox, 0));

        // The deletion checks act on a copy made through a JsonUtility round trip, so they also
        // show that the records survive serialization.
        var copy = JsonUtility.FromJson<PlayerData>(JsonUtility.ToJson(data));
        Assert.Equal(HiddenObjectState.ACTIVATED, copy.GetHiddenObjectFoundState(fox, 1));
        copy.DeleteHiddenObjectsFoundType(fox);
        Assert.False(copy.ContainsHiddenObjectFound(fox));
        Assert.Equal(HiddenObjectState.NONE, copy.GetHiddenObjectFoundState(fox, 0));
        Assert.Equal(HiddenObjectState.ACTIVATED, copy.GetHiddenObjectFoundState(owl, 0));
    }
}
