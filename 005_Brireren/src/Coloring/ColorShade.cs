/*
 * The three shade levels, from light to dark.
 */
namespace Brireren.Coloring;

public enum ColorShade
{
    Light,
    Medium,
    Dark
}
