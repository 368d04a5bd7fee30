/*
 * Installer technologies, numbered from 1, so a default zero value matches none.
 */
namespace Brireren.Deployments;

public enum DeploymentTargetType
{
    Squirrel = 1,
    InnoSetup,
    Msix
}
