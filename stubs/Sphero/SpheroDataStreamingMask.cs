// Stands in for the Sphero SDK's SpheroDataStreamingMask: which sensor readings a robot puts in the data
// it streams (flags, combined with |).
[System.Flags]
public enum SpheroDataStreamingMask
{
	AccelerometerFilteredAll = 1,
	IMUAnglesFilteredAll = 2,
	QuaternionAll = 4
}
