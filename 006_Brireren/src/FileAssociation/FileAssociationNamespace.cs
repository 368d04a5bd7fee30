/*
 * The start-up base imports the namespace Brireren.FileAssociation (`using FileAssociation;`), but
 * everything it calls for file associations lives in Orc.FileAssociation (IApplicationRegistrationService,
 * ApplicationInfo) and in Brireren (FileAssociationsInfo); no caller needs a type here, so the
 * namespace is declared empty.
 */
namespace Brireren.FileAssociation
{
}
