using System;

// Keeps track of collected and inventory pet information.
[System.Serializable]
public class PetInformation
{
	// Type of pet
	public PetType petType;

	// Pet level
	public int level;

	// Attribute managed by pet
	public float attribute;

	// Item ID
	public string id;

	/// <summary>
	/// Defaults mark the pet as invalid with an empty id; level and attribute stay at zero.
	/// </summary>
	public PetInformation()
	{
		this.petType = PetType.Invalid;
		this.id = String.Empty;
	}

	// Pet Info
	// [ Pet Type
	// Pet Level
	// Pet Attribute
	// Pet Item ID ]
	public PetInformation( PetType petType, int level, float attribute, string id )
	{
		this.petType = petType;
		this.level = level;
		this.attribute = attribute;
		this.id = id;
	}
}
