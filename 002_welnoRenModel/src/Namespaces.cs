// Namespaces that the model's files import but that hold nothing they use: declared here so that
// those using directives resolve.
namespace welnoRen.ConfigurationManager { }
namespace welnoRen.Extensions { }
namespace welnoRen.Model.Data.Database { }
namespace welnoRen.Model.Extensions { }
namespace welnoRen.Model.Threading { }
namespace welnoRen.Model.Types { }
