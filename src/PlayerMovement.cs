/*
 * Moves a CharacterController-driven player each frame from keyboard axes and mouse input, in a
 * fixed order: read input, turn the body and pitch the camera pivot, move along a smoothed
 * horizontal vector, apply gravity with a separate Move call, then drive the animator.
 * HandleMovement writes the smoothed vector currentMove, and HandleAnimation reads it later in the
 * same frame. Start needs a CharacterController on the object and an Animator in its children, and
 * cameraPivot must be assigned.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [Header("Movement")]
    public float walkSpeed = 4.5f;
    public float sprintSpeed = 8f;
    public float smoothTime = 0.1f;

    [Header("Gravity")]
    public float gravity = -9.81f;
    public float groundDistance = 0.3f;
    public LayerMask groundMask;

    [Header("Mouse Look")]
    public float mouseSensitivity = 100f;
    public Transform cameraPivot;

    CharacterController controller;
    Animator animator;

    /// <summary>
    /// Only the y component is used; it carries falling speed from frame to frame.
    /// </summary>
    Vector3 velocity;
    /// <summary>
    /// Smoothed world-space direction whose length stays at most about 1; speed is applied only
    /// when it is passed to Move.
    /// </summary>
    Vector3 currentMove;
    /// <summary>
    /// SmoothDamp's rate state, which must persist between frames for the easing to stay
    /// continuous.
    /// </summary>
    Vector3 moveVelocity;

    float xRotation;
    bool isGrounded;
    Vector2 input;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        animator = GetComponentInChildren<Animator>();

        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        HandleInput();
        HandleMouseLook();
        HandleMovement();
        HandleGravity();
        HandleAnimation();
    }

    void HandleInput()
    {
        input.x = Input.GetAxisRaw("Horizontal");
        input.y = Input.GetAxisRaw("Vertical");

        // Diagonal input (1,1) has length 1.414, so it is scaled to about 0.707 per axis and
        // diagonal movement is no faster than straight movement.
        if (input.sqrMagnitude > 1f)
            input.Normalize();
    }

    void HandleMouseLook()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        // Subtracting makes upward mouse motion tilt the pivot upward; the clamp keeps the pitch
        // between 40 degrees up and 80 degrees down.
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -40f, 80f);

        cameraPivot.localRotation = Quaternion.Euler(xRotation, 0, 0);
        // Yaw turns the whole body, so the transform.forward that HandleMovement uses follows the
        // view.
        transform.Rotate(Vector3.up * mouseX);
    }

    void HandleMovement()
    {
        Vector3 moveInput = transform.right * input.x + transform.forward * input.y;

        // Sprint multiplies the smoothed vector afterwards, so a speed change takes effect at once
        // while the direction still eases.
        float targetSpeed = Input.GetKey(KeyCode.LeftShift)
            ? sprintSpeed
            : walkSpeed;

        currentMove = Vector3.SmoothDamp(
            currentMove,
            moveInput,
            ref moveVelocity,
            smoothTime
        );

        controller.Move(currentMove * targetSpeed * Time.deltaTime);
    }

    void HandleGravity()
    {
        // The probe sphere sits 1.1 units below the pivot, and the gizmo draws the same spot, so
        // the two offsets must be changed together.
        isGrounded = Physics.CheckSphere(
            transform.position + Vector3.down * 1.1f,
            groundDistance,
            groundMask
        );

        if (isGrounded && velocity.y < 0)
        {
            // A small downward value keeps the controller pressed to the ground instead of letting
            // the fall speed build up while grounded.
            velocity.y = -2f;
        }

        // At 60 fps the default gravity adds about -0.16 per frame.
        velocity.y += gravity * Time.deltaTime;
        controller.Move(velocity * Time.deltaTime);
    }

    void HandleAnimation()
    {
        // Speed is scaled to 0.5 for walking and 1 for sprinting, so full walking input sends
        // about 0.5.
        float speedScale = Input.GetKey(KeyCode.LeftShift) ? 1f : 0.5f;

        // Converting to local space makes MoveX the strafe part and MoveY the forward part.
        Vector3 localMove = transform.InverseTransformDirection(currentMove);

        animator.SetFloat("MoveX", localMove.x, 0.1f, Time.deltaTime);
        animator.SetFloat("MoveY", localMove.z, 0.1f, Time.deltaTime);
        animator.SetFloat("Speed", currentMove.magnitude * speedScale, 0.1f, Time.deltaTime);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position + Vector3.down * 1.1f, groundDistance);
    }
}
