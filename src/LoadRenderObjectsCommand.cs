/*
 * Builds the 3D match scene by loading prefabs through ResourceLoader one after another and
 * handing each instance to the RenderObjectController singleton. RunInternal runs the loaders in a
 * fixed order. The field comes first because it sets the field member, and the objectRoot of that
 * field parents the fielders, runners, bat and ball created later. Each loader waits for its
 * asynchronous request, instantiates the asset under a chosen parent and passes the component to a
 * matching Init method on the controller. Once everything exists, the controller is put into its
 * batting setup and unreferenced assets are released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadRenderObjectsCommand : TypedBaseCommand<LoadRenderObjectsCommand>
{
  /// <summary>
  /// Set by LoadField and read by every later loader as the parent for scene objects, so it must be
  /// assigned before they run.
  /// </summary>
  private Field field;

  protected override IEnumerator RunInternal()
  {
    // Called before any loader, since each one reads RenderObjectController.instance.
    RenderObjectController.Init();

    yield return StartCoroutine(LoadField());
    yield return StartCoroutine(LoadFieldCamera());
    yield return StartCoroutine(LoadFielders());
    yield return StartCoroutine(LoadRunners());
    yield return StartCoroutine(LoadBat());
    yield return StartCoroutine(LoadBall());

    RenderObjectController.instance.PrepareBatting();

    // Lets one frame pass after setup before Resources.UnloadUnusedAssets, which frees loaded
    // assets that no live object still references.
    yield return null;

    Resources.UnloadUnusedAssets();

    yield return null;
  }

  private IEnumerator LoadField()
  {
    var req = LoadPrefab("Stadium/Field");
    yield return req.asyncOperation;
    field = Instantiate((GameObject) req.asset, RenderObjectController.instance.transform).GetComponent<Field>();

    var reqBundle = LoadPrefab("Stadium/Stadium001Bundle");
    yield return reqBundle.asyncOperation;
    var ballparkBundlePrefab = ((GameObject) reqBundle.asset).GetComponent<BallparkBundle>();

    // Stadium, field and skybox are each instantiated in their own frame under the Field object,
    // which spreads the cost over three frames.
    field.stadium = Instantiate(ballparkBundlePrefab.stadiumPrefab, field.transform);
    yield return null;

    field.field = Instantiate(ballparkBundlePrefab.fieldPrefab, field.transform);
    yield return null;

    field.skybox = Instantiate(ballparkBundlePrefab.skyboxPrefab, field.transform);
    yield return null;

    req = LoadPrefab("Stadium/RTT_Prefab");
    yield return req.asyncOperation;
    field.rttRoot = Instantiate((GameObject) req.asset, field.transform);

    // Runs only after stadium, field, skybox and rttRoot are attached, so Field.Init sees all four
    // children.
    field.Init();
    RenderObjectController.instance.InitField(field);
    RenderObjectController.instance.InitLightmap(ballparkBundlePrefab.lightmapTextures);
  }

  private IEnumerator LoadFieldCamera()
  {
    var req = LoadPrefab("Stadium/FieldCamera");
    yield return req.asyncOperation;
    var fieldCamera = Instantiate((GameObject) req.asset, RenderObjectController.instance.transform).GetComponent<FieldCamera>();
    RenderObjectController.instance.InitFieldCamera(fieldCamera);
  }

  private IEnumerator LoadFielders()
  {
    var req = LoadPrefab("Render/Fielder");
    yield return req.asyncOperation;

    var fielderPrefab = (GameObject) req.asset;
    var fielders = new FielderController[9];

    // Index i maps to PlayerPosition i + 1, so the nine fielders cover enum values 1 through 9,
    // and each GameObject is named after its position.
    for(var i = 0; i < 9; ++i)
    {
      var playerPosition = (PlayerPosition) (i + 1);
      fielders[i] = InstantiateFielder(fielderPrefab, playerPosition);
    }

    RenderObjectController.instance.InitFielders(fielders);
  }

  private FielderController InstantiateFielder(GameObject fielderPrefab, PlayerPosition playerPosition)
  {
    var fielder = Instantiate(fielderPrefab, field.objectRoot, playerPosition.ToString()).GetComponent<FielderController>();
    fielder.Init();
    fielder.SetPosition(playerPosition);
    return fielder;
  }

  private IEnumerator LoadRunners()
  {
    var req = LoadPrefab("Render/Batter");
    yield return req.asyncOperation;

    var batterPrefab = (GameObject) req.asset;
    var runners = new BatterController[4];

    // Slot 0 becomes the batter named "Batter", and slots 1 to 3 become runners named "Runner1" to
    // "Runner3".
    for(var i = 0; i < 4; ++i)
    {
      runners[i] = InstantiateRunner(batterPrefab, i);
    }
    RenderObjectController.instance.InitRunners(runners);
  }

  private BatterController InstantiateRunner(GameObject prefab, int i)
  {
    var runner = Instantiate(prefab, field.objectRoot, GetRunnerName(i)).GetComponent<BatterController>();
    runner.Init(i == 0 ? BatterController.Role.Batter : BatterController.Role.Runner);
    return runner;
  }

  private string GetRunnerName(int i)
  {
    return i == 0 ? "Batter" : "Runner" + i;
  }

  private IEnumerator LoadBat()
  {
    var req = LoadPrefab("Render/Bat");
    yield return req.asyncOperation;
    var batController = Instantiate((GameObject) req.asset, field.objectRoot).GetComponent<BatController>();
    RenderObjectController.instance.InitBat(batController);
  }

  private IEnumerator LoadBall()
  {
    var req = LoadPrefab("Render/BallShadow");
    yield return req.asyncOperation;

    // The shadow is created first so it can be assigned to the ball controller before the
    // controller is registered.
    var ballShadow = Instantiate((GameObject) req.asset, field.objectRoot);

    req = LoadPrefab("Render/Ball");
    yield return req.asyncOperation;
    var ballController = Instantiate((GameObject) req.asset, field.objectRoot).GetComponent<BallController>();
    ballController.ballShadow = ballShadow;
    RenderObjectController.instance.InitBall(ballController);
  }

  private ResourceLoader.IRequestAdapter LoadPrefab(string path)
  {
    var req = ResourceLoader.LoadAsync(path, typeof(GameObject));

    // Logs the missing path but still returns the null request to the caller.
    if(req == null)
    {
      Debug.LogError("Unable to find resource: " + path);
    }

    return req;
  }

  /// <summary>
  /// Names the copy after the prefab, replacing the "(Clone)" suffix that Object.Instantiate adds.
  /// </summary>
  private GameObject Instantiate(GameObject prefab, Transform parent) 
  {
    return Instantiate(prefab, parent, prefab.name);
  }

  private GameObject Instantiate(GameObject prefab, Transform parent, string name) 
  {
    var obj = (GameObject)Object.Instantiate(prefab);
    obj.name = name;
    // Attaches the new object under parent through TransformHelper.AddChildLocal after it has been
    // named.
    TransformHelper.AddChildLocal(parent, obj.transform);
    return obj;
  }
}
