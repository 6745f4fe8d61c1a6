/*
 * A WCF endpoint behavior, also usable from configuration, that adds a message inspector on the
 * service side. The inspector forces every fault reply to go out with HTTP status 200 OK. It
 * leaves requests and non-fault replies as they are.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Configuration;
using System.Net;


namespace Helpers.Extensions
{
	/// <summary>Config extension to enable calling WCF services by Microsoft Silverlight.</summary>
	public class SilverlightFaultBehavior : BehaviorExtensionElement, IEndpointBehavior
	{
		private class SilverlightFaultMessageInspector : IDispatchMessageInspector
		{
			public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
			{
				return null;
			}

			public void BeforeSendReply(ref Message reply, object correlationState)
			{
				// A null reply or a non-fault reply keeps its original HTTP status.
				if (reply != null && reply.IsFault)
				{
					var property = new HttpResponseMessageProperty();
					property.StatusCode = HttpStatusCode.OK;
					// Assigning by name replaces any HTTP response property already on the reply,
					// so this status is the one sent.
					reply.Properties[HttpResponseMessageProperty.Name] = property;
				}
			}
		}

		#region IEndpointBehavior Members

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}


		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
		}


		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
			// Only the dispatch side gets an inspector, because ApplyClientBehavior is empty, so
			// client endpoints are unaffected.
			if (endpointDispatcher != null)
			{
				SilverlightFaultMessageInspector inspector = new SilverlightFaultMessageInspector();
				endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);
			}
		}


		public void Validate(ServiceEndpoint endpoint)
		{
		}

		#endregion

		#region BehaviorExtensionElement

		public override Type BehaviorType
		{
			get
			{
				return typeof(SilverlightFaultBehavior);
			}
		}


		/// <summary>
		/// Configuration gets a new instance for each call, matching the type that BehaviorType
		/// reports.
		/// </summary>
		protected override object CreateBehavior()
		{
			return new SilverlightFaultBehavior();
		}

		#endregion
	}
}
