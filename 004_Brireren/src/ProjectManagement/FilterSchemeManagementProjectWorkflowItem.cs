/*
 * Plugs per-project filter scheme handling into the shared base workflow and lets the host supply
 * the reflection service for each project. ReflectionServiceResolver must be assigned before the
 * base asks for a reflection service; while it is null, that call throws a NullReferenceException.
 * The four public `new` methods forward to the base handlers. This lets code outside the class
 * hierarchy report filter scheme updates, saves, loads and changes of the selected filter.
 */
namespace Brireren.ProjectManagement
{
    using System;

    using Catel.IoC;
    using Catel.Services;

    using Brireren.Services;

    using Orc.FilterBuilder;
    using Orc.ProjectManagement;

    internal sealed class FilterSchemeManagementProjectWorkflowItem : FilterSchemeManagementProjectWorkflowItemBase
    {
        public FilterSchemeManagementProjectWorkflowItem(IDispatcherService dispatcherService, IProjectManager projectManager, IProjectSettingLocationService projectSettingLocationService, ITypeFactory typeFactory, IServiceLocator serviceLocator, IProjectSettingsService projectSettingsService, IProjectScopeService projectScopeService, IProjectStateService projectStateService)
            : base(dispatcherService, projectManager, projectSettingLocationService, typeFactory, serviceLocator, projectSettingsService, projectScopeService, projectStateService)
        {
        }

        public Func<IProject, IReflectionService> ReflectionServiceResolver { get; set; }

        protected override IReflectionService ResolveReflectionServiceInstance(IProject project)
        {
            // The resolver runs on every call, so it alone decides whether each project gets a
            // shared or a fresh reflection service.
            return ReflectionServiceResolver(project);
        }

        public new void OnFilterSchemesUpdated(IFilterSchemeManager filterSchemeManager) => base.OnFilterSchemesUpdated(filterSchemeManager);

        public new void OnFilterSchemesSaved(IFilterSchemeManager filterSchemeManager) => base.OnFilterSchemesSaved(filterSchemeManager);

        public new void OnFilterSchemesLoaded(IFilterSchemeManager filterSchemeManager) => base.OnFilterSchemesLoaded(filterSchemeManager);

        public new void OnSelectedFilterChanged(IFilterService filterService, object tag) => base.OnSelectedFilterChanged(filterService, tag);
    }
}
