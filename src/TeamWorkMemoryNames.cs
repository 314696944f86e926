// This is the simple way to address multuple WorkMemories at the same time
public enum TeamWorkMemoryNames {Generic=0,FireField,ForceField,Unknown}
