using UnityEngine;
using Xunit;

public class RaceLeafTests : EngineTest
{
    [Fact]
    public void RoadBlockArrowsCycleThroughTheirPlaces()
    {
        var go = new GameObject("RoadBlock");
        var arrows = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            arrows[i] = new GameObject("Arrow" + i).transform;
            arrows[i].SetParent(go.transform);
            arrows[i].localPosition = new Vector3(i, 0, 0);
        }
        Engine.BeginLoad();
        RoadBlock block = go.AddComponent<RoadBlock>();
        block.obj = arrows;
        Engine.EndLoad();
        block.flash();
        block.flash();
        Assert.Equal(new Vector3(1, 0, 0), arrows[0].localPosition);
        Assert.Equal(new Vector3(2, 0, 0), arrows[1].localPosition);
        Assert.Equal(new Vector3(0, 0, 0), arrows[2].localPosition);
        Engine.Run(block.flashTime + 0.05f);
        Assert.Equal(new Vector3(2, 0, 0), arrows[0].localPosition);
    }

    [Fact]
    public void SkidmarksLayAStripOfMarks()
    {
        var go = new GameObject("Skidmarks", typeof(MeshFilter), typeof(MeshRenderer));
        XSkidmarks marks = go.AddComponent<XSkidmarks>();
        Engine.Step();
        int last = -1;
        for (int i = 0; i < 5; i++) last = marks.AddSkidMark(new Vector3(0, 0, i), Vector3.up, 1f, last);
        Engine.Step();
        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        Assert.Equal(4, last);
        Assert.True(mesh.triangles.Length >= 4 * 6);
    }
}
