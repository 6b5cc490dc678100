using System;
using CommLayer;
using FeatureAoc;
using FeatureGenerics;
using NetworkLayout;
using Utility;
using Xunit;

public class ScriptTests
{
    private readonly NetworkNode _node = new NetworkNode();
    private readonly StandInDevice _device;

    public ScriptTests()
    {
        _device = new StandInDevice(_node);
    }

    public static TheoryData<string> ScriptIds => new TheoryData<string>
    {
        PluginRegistry.ReadFromDeviceScriptId,
        PluginRegistry.ValidateDataScriptId,
        PluginRegistry.SaveToParameterMemoryScriptId,
        PluginRegistry.WriteToDeviceScriptId
    };

    [Theory]
    [MemberData(nameof(ScriptIds))]
    public void WrittenValuesReadBack(string scriptId)
    {
        int version = Host.Version(scriptId);
        AocViewModelData written = Host.Model(version, true, 700);
        Host.Write(written, scriptId, _device, _node);

        AocViewModelData read = Host.Model(version);
        // The default period is 4000, so clearing it first proves the 4000 asserted below was read
        // from the device.
        read.PwmPeriod = 0;
        Host.Read(read, scriptId, _device, _node);

        Assert.True(read.FeatureEnabled);
        Assert.Equal(700, read.AocValue.Value);
        if (version == 3)
        {
            Assert.Equal(4000, read.PwmPeriod);
            Assert.Equal(2333, read.PwmWidth);
            Assert.True(read.PwmEnabled);
            read.Validate();
            Assert.True(read.IsValid);
        }
    }

    [Theory]
    [MemberData(nameof(ScriptIds))]
    public void DisablingReadsBackAsDisabled(string scriptId)
    {
        int version = Host.Version(scriptId);
        Host.Write(Host.Model(version, true, 700), scriptId, _device, _node);
        // The second write overwrites the first one at the same place, so the read must see the
        // disabled state.
        Host.Write(Host.Model(version, false, 700), scriptId, _device, _node);

        AocViewModelData read = Host.Model(version);
        // Presetting true shows that false comes from the read and not from the model's initial
        // state.
        read.FeatureEnabled = true;
        Host.Read(read, scriptId, _device, _node);

        Assert.False(read.FeatureEnabled);
    }

    [Theory]
    [InlineData(PluginRegistry.ReadFromDeviceScriptId, 500)]
    [InlineData(PluginRegistry.ValidateDataScriptId, 500)]
    [InlineData(PluginRegistry.WriteToDeviceScriptId, 500)]
    [InlineData(PluginRegistry.SaveToParameterMemoryScriptId, 300)]
    public void ReadValueOf300IsDroppedButFromParameterMemory(string scriptId, int expected)
    {
        int version = Host.Version(scriptId);
        Host.Write(Host.Model(version, true, 300), scriptId, _device, _node);

        AocViewModelData read = Host.Model(version);
        read.AocValue.Value = 500;
        Host.Read(read, scriptId, _device, _node);

        Assert.Equal(expected, read.AocValue.Value);
    }

    [Fact]
    public void ValueAboveHighestAcceptedIsRefusedBeforeWriting()
    {
        // The value is one above table entry 13, which this test treats as the highest accepted
        // value.
        AocViewModelData model = Host.Model(1, true, ResourceTables.GetIntEntry(13) + 1);
        var handler = Host.Handler(model, PluginRegistry.ValidateDataScriptId, _device, _node);

        Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        // All 255 bytes of the bank from address 0 still being zero shows that the refused write
        // put nothing on the device.
        Assert.All(_device.ReadMemoryBank(_node, (ushort)ResourceTables.GetIntEntry(7), 0, 255), b => Assert.Equal(0, b));
    }

    [Fact]
    public void PwmEnableFlagIsBit7OfTheWidthsHighByte()
    {
        ushort bank = (ushort)ResourceTables.GetIntEntry(6);
        byte address = (byte)ResourceTables.GetIntEntry(5);
        Host.Write(Host.Model(3, true, 700), PluginRegistry.WriteToDeviceScriptId, _device, _node);

        byte[] block = _device.ReadMemoryBank(_node, bank, address, 4);
        Assert.Equal(new byte[] { 0xA0, 0x0F, 0x1D, 0x89 }, block);

        // Only bit 7 of the fourth byte is cleared; the bank is unlocked and the block written
        // back at the same address.
        block[3] &= 0x7F;
        _device.UnlockMemoryBank(_node, bank);
        _device.WriteMemoryBank(_node, bank, address, block);
        AocViewModelData read = Host.Model(3);
        Host.Read(read, PluginRegistry.WriteToDeviceScriptId, _device, _node);

        Assert.False(read.PwmEnabled);
        // The width still reads 2333, so clearing the flag bit leaves the width bits alone.
        Assert.Equal(2333, read.PwmWidth);
    }

    [Fact]
    public void UnknownScriptIdGivesNull()
    {
        Assert.Null(Host.Plugin.GetScript("Unknown", _device));
    }
}
