/// <summary>
/// Holds a single Barbarian pet entry. GetPetConsts returns it only when its pet type matches and
/// its petName is non-empty, while IsPetItemSet checks the type alone.
/// </summary>
public class SchemaTBTablePetSetPart
{
    public SchemaTBTableBuilding.SchemaPetshop Barbarian;

    public bool IsPetItemSet( PetType type )
    {
        return Barbarian.petType == type;
    }

    public SchemaTBTableBuilding.SchemaPetshop GetPetConsts( PetType petType )
    {
        if( Barbarian.petType == petType && !string.IsNullOrEmpty( Barbarian.petName ) )
        {
            return Barbarian;
        }
        return null;
    }
}
