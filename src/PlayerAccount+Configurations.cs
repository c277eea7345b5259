/*
 * Describes the spin-wheel state that PlayerAccount deserializes from cloud-script replies: a free
 * and a premium configuration, each with flags, a target and a list of pie segments.
 */
using System.Collections.Generic;

public class PlayerAccountSpinConfigurationPie
{
    public string Type;
    public int Value;
}

public class PlayerAccountSpinConfiguration
{
    public int Target;
    public bool Premium;
    public bool CanSpin;
    public bool VideoSpinAvailable;
    public bool cancelled;
    public List<PlayerAccountSpinConfigurationPie> Pies;

    public PlayerAccountSpinConfiguration()
    {
        Pies = new List<PlayerAccountSpinConfigurationPie>();
    }
}

public class PlayerAccountSpinConfigurations
{
    public PlayerAccountSpinConfiguration Free;
    public PlayerAccountSpinConfiguration Premium;

    public PlayerAccountSpinConfigurations()
    {
        Free = new PlayerAccountSpinConfiguration();
        Premium = new PlayerAccountSpinConfiguration();
        // Marks the second entry as premium; Free keeps the default false.
        Premium.Premium = true;
    }
}
