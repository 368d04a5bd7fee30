/*
 * Wraps a logic context scope in an IDisposable. Creating the token calls Initialize for the tag,
 * and disposing it calls Release for the same tag, so a using block keeps the scope open exactly
 * for its body.
 */
using System;
using Catel;

namespace Brireren.Services
{
    public static class ILogicContextServiceExtensions
    {
        public static IDisposable DisposableContext(this ILogicContextService logicContextService, object scopeTag)
        {
            Argument.IsNotNull(nameof(logicContextService), logicContextService);

            return new DisposableToken<ILogicContextService>(logicContextService,
                token => logicContextService.Initialize(scopeTag),
                token => logicContextService.Release(scopeTag));
        }
    }
}
