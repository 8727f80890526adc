// The game's own enum (missing from the sources): only the field DistrictData.districtType uses it, no value is read.
public enum DistrictType
{
	NORMAL
}
