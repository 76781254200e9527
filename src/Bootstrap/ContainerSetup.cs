/*
 * Registers nothing: the body of ConfigureContainer is empty.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Bootstrap
{
    internal static class ContainerSetup
	{
		internal static void ConfigureContainer(IServiceCollection services)
		{
		}
	}
}
