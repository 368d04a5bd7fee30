/*
 * Chooses 24- or 12-hour display; Hours24 is zero, so it is the default value.
 */
namespace Brireren.Data;

public enum TimeFormat
{
    Hours24 = 0x00,
    Hours12 = 0x01
}
