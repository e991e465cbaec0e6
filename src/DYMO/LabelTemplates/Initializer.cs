/*
 * Declares an empty public Initializer class in the DYMO.LabelTemplates namespace; it has no
 * fields, methods or explicit constructor, so creating one does nothing.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System.Resources;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.LabelTemplates.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Helpers;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;

namespace DYMO.LabelTemplates
{
    public class Initializer
    {
    }
}
